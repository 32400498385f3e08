/*
 * Registers a new fleet through two commands: one lets the repository generate the identity, the
 * other takes it from the caller. Both first reject a name already in use through PreValidacao,
 * and the supplied-identity path also rejects an identity that already exists. Both then reach the
 * private Handle, which builds the Frota aggregate, adds it inside a unit of work and reports
 * FrotaCadastrada.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Frotas.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoFrota;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Frotas
{
    internal sealed class CasoUsoCadastrarFrota
        : CommandHandler<CadastrarFrota>, CommandHandler<CadastrarFrotaComIdentidade>
    {
        private readonly RepositorioFrota repositorioFrota;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarFrota(RepositorioFrota repositorioFrota, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioFrota = repositorioFrota;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarFrota request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome, request.ChecklistVeiculo);

            // PreValidacao returns null when the name is free and an event list otherwise, so null
            // here means carry on.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null)
                return erros;

            // The identity is requested only after validation passes, so no identity is asked for
            // when the name is rejected.
            var identidade = await repositorioFrota.CriarNovaIdentidade(cancellationToken).NoSync();

            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarFrotaComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome, request.ChecklistVeiculo);

            // The name is checked before the identity. A request that conflicts on both therefore
            // gets only NomeFrotaJaExiste.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null)
                return erros;

            var identidade = new IdentidadeFrota(request.Identidade);

            var identidadeEncontrada = await repositorioFrota.Existe(identidade, cancellationToken).NoSync();

            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeFrotaJaExiste(request.Identidade));

            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }

        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var nomeFoiEncontrado = await repositorioFrota.NomeExiste(atributos.Nome, cancellationToken).NoSync();

            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeFrotaJaExiste(atributos.Nome.Valor));

            return null;
        }

        /// <summary>
        /// This is the shared final step for both commands, and it assumes the caller has already
        /// validated the name and the identity. The returned event carries the identity and name
        /// read back from the new aggregate.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeFrota identidade, Atributos atributos, CadastrarFrota request, CancellationToken cancellationToken)
        {
            var frota = new Frota(identidade, atributos.Nome, atributos.ChecklistVeiculo);

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioFrota.Adicionar(frota, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new FrotaCadastrada(frota.Identidade.Valor, frota.Nome.Valor));
        }

        /// <summary>
        /// Turns the raw request fields into domain values once, so both handlers and PreValidacao
        /// work with the same objects.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly IdentidadeChecklistVeiculo ChecklistVeiculo;

            public Atributos(string nome, int? checklistVeiculo)
            {
                Nome = new NomeEntidade(nome);
                // A missing checklist stays null rather than becoming an identity. For example,
                // ChecklistVeiculo 7 gives IdentidadeChecklistVeiculo(7), while no value gives
                // null.
                ChecklistVeiculo = checklistVeiculo.HasValue ? new IdentidadeChecklistVeiculo(checklistVeiculo.Value) : null;
            }
        }
    }
}
