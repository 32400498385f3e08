/*
 * Registers a new vehicle checklist through two commands. One has the repository generate the
 * identity; the other uses a caller-supplied identity and refuses it if it already exists. Both
 * commands wrap the name in an Atributos value and pass the same name-uniqueness check. They then
 * share a private Handle that constructs the aggregate, adds it inside a unit of work and returns
 * the registered event. The validation step returns null to mean the flow may continue.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsVeiculo.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistVeiculo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Infrastructure.DependencyInversion.Extensions;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ChecklistsVeiculo
{
    internal sealed class CasoUsoCadastrarChecklistVeiculo :
        CommandHandler<CadastrarChecklistVeiculo>,
        CommandHandler<CadastrarChecklistVeiculoComIdentidade>
    {
        private readonly RepositorioChecklistVeiculo repositorioChecklistVeiculo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarChecklistVeiculo(RepositorioChecklistVeiculo repositorioChecklistVeiculo, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioChecklistVeiculo = repositorioChecklistVeiculo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarChecklistVeiculo request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome);

            // The name check runs before a new identity is created, so a duplicate name never
            // consumes a generated identity.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            IdentidadeChecklistVeiculo identidade = await repositorioChecklistVeiculo.CriarNovaIdentidade(cancellationToken).NoSync();
            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarChecklistVeiculoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            var identidade = new IdentidadeChecklistVeiculo(request.Identidade);

            // The identity is checked only after the name passes. When both collide, the caller
            // sees the duplicate-name event alone.
            bool identidadeEncontrada = await this.repositorioChecklistVeiculo.Existe(identidade, cancellationToken).NoSync();
            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeChecklistVeiculoJaExiste(request.Identidade));

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        /// <summary>
        /// Yields a list holding the duplicate-name event when the name is taken, otherwise null,
        /// which both public handlers read as success.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            bool nomeFoiEncontrado = await this.repositorioChecklistVeiculo.NomeExiste(
                nome: atributos.Nome,
                cancellationToken: cancellationToken
            ).NoSync();
            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeChecklistVeiculoJaExiste(atributos.Nome.Valor));

            return null;
        }

        /// <summary>
        /// Common final step for both commands. It relies on the callers' earlier checks and
        /// validates nothing itself.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeChecklistVeiculo identidade, Atributos atributos, CancellationToken cancellationToken)
        {
            var checklistVeiculo = new ChecklistVeiculo
            (
                identidade: identidade,
                nome: atributos.Nome
            );

            using (UnitOfWork unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await this.repositorioChecklistVeiculo.Adicionar(checklistVeiculo, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event values come from the aggregate just built, not from the request fields.
            return Resultado.Evento(new ChecklistVeiculoCadastrado(checklistVeiculo.Identidade.Valor, checklistVeiculo.Nome.Valor));
        }

        /// <summary>
        /// Wraps the request name as a NomeEntidade once, so validation and construction use the
        /// same value.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;

            public Atributos(string nome)
            {
                this.Nome = new NomeEntidade(nome);
            }
        }
    }
}
