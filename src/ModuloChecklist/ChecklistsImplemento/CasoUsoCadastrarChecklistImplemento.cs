/*
 * Registers a new implement checklist through two commands. One lets the repository generate the
 * identity; the other takes an identity from the caller and refuses it when it is already in use.
 * Both wrap the name once in an Atributos value and run the same name-uniqueness check. Both then
 * reach a shared private Handle, which builds the aggregate, adds it inside a unit of work and
 * returns the registered event. A null result from the validation step means no errors and lets
 * the flow continue.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistImplemento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Infrastructure.DependencyInversion.Extensions;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ChecklistsImplemento
{
    internal sealed class CasoUsoCadastrarChecklistImplemento :
        CommandHandler<CadastrarChecklistImplemento>,
        CommandHandler<CadastrarChecklistImplementoComIdentidade>
    {
        private readonly RepositorioChecklistImplemento repositorioChecklistImplemento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarChecklistImplemento(RepositorioChecklistImplemento repositorioChecklistImplemento, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioChecklistImplemento = repositorioChecklistImplemento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarChecklistImplemento request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome);

            // The name is validated before an identity is requested, so a rejected name does not
            // consume a freshly created identity.
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            IdentidadeChecklistImplemento identidade = await repositorioChecklistImplemento.CriarNovaIdentidade(cancellationToken).NoSync();
            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarChecklistImplementoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            if (erros != null)
                return erros;

            var identidade = new IdentidadeChecklistImplemento(request.Identidade);

            // The caller's identity is checked after the name. A request that repeats both an
            // existing name and an existing identity therefore reports only the name conflict.
            bool identidadeEncontrada = await this.repositorioChecklistImplemento.Existe(identidade, cancellationToken).NoSync();
            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeChecklistImplementoJaExiste(request.Identidade));

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        /// <summary>
        /// Returns a list holding the duplicate-name event, or null when the name is free. Callers
        /// treat null as the signal to proceed.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            bool nomeFoiEncontrado = await this.repositorioChecklistImplemento.NomeExiste(
                nome: atributos.Nome,
                cancellationToken: cancellationToken
            ).NoSync();
            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeChecklistImplementoJaExiste(atributos.Nome.Valor));

            return null;
        }

        /// <summary>
        /// Final step shared by both commands. It expects the name and identity to have been
        /// checked already and performs no checks of its own.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeChecklistImplemento identidade, Atributos atributos, CancellationToken cancellationToken)
        {
            var checklistImplemento = new ChecklistImplemento
            (
                identidade: identidade,
                nome: atributos.Nome
            );

            using (UnitOfWork unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await this.repositorioChecklistImplemento.Adicionar(checklistImplemento, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event values are read back from the constructed aggregate rather than from the
            // request.
            return Resultado.Evento(new ChecklistImplementoCadastrado(checklistImplemento.Identidade.Valor, checklistImplemento.Nome.Valor));
        }

        /// <summary>
        /// Carries the request name already wrapped as a NomeEntidade, so both commands build it
        /// the same way before validation and construction.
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
