/*
 * Registers a new checklist item for implements, either with an identity the repository generates
 * or with one the caller supplies. Both public Handle overloads build the same Atributos value,
 * run PreValidacao, and then pass to a private Handle that builds and persists the item. The
 * supplied-identity path also rejects an identity that already exists. PreValidacao returns null
 * to mean that every check passed, and any non-null result is returned straight away as the
 * command's outcome.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ItensChecklistImplemento.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistImplemento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoItemChecklistImplemento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloChecklist.ItensChecklistImplemento
{
    internal sealed class CasoUsoCadastrarItemChecklistImplemento : CommandHandler<CadastrarItemChecklistImplemento>, CommandHandler<CadastrarItemChecklistImplementoComIdentidade>
    {
        readonly RepositorioItemChecklistImplemento repositorioItemChecklistImplemento;

        readonly RepositorioChecklistImplemento     repositorioChecklistImplemento;

        readonly UnitOfWorkFactory                  unitOfWorkFactory;

        public CasoUsoCadastrarItemChecklistImplemento(
            RepositorioItemChecklistImplemento repositorioItemChecklistImplemento,
            RepositorioChecklistImplemento     repositorioChecklistImplemento,
            UnitOfWorkFactory                  unitOfWorkFactory)
        {
            this.repositorioItemChecklistImplemento = repositorioItemChecklistImplemento;
            this.unitOfWorkFactory                  = unitOfWorkFactory;
            this.repositorioChecklistImplemento     = repositorioChecklistImplemento;
        }

        /// <summary>
        /// Path for commands without an identity: the identity is generated only after validation
        /// succeeds.
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarItemChecklistImplemento request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.ChecklistImplemento, request.Nome);

            IEnumerable<EventMessage> erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null)
                return erros;

            // Because this call comes after PreValidacao, a rejected command never reaches
            // CriarNovaIdentidade.
            IdentidadeItemChecklistImplemento identidade = await repositorioItemChecklistImplemento.CriarNovaIdentidade(cancellationToken).NoSync();

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        /// <summary>
        /// Path for commands that carry their own identity; it validates the attributes the same
        /// way, then checks that the identity is free.
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarItemChecklistImplementoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.ChecklistImplemento, request.Nome);

            IEnumerable<EventMessage> erros = await PreValidacao(atributos, cancellationToken).NoSync();

            if (erros != null)
                return erros;

            var identidade = new IdentidadeItemChecklistImplemento(request.Identidade);

            // The identity is checked only after PreValidacao, so a command with both a taken name
            // and a taken identity is reported as a name conflict.
            bool identidadeEncontrada = await repositorioItemChecklistImplemento.Existe(identidade, cancellationToken).NoSync();

            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeItemChecklistImplementoJaExiste(request.Identidade));

            return await Handle(identidade, atributos, cancellationToken).NoSync();
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. A duplicate name is reported before a
        /// missing parent checklist, so a command with both problems gets only
        /// NomeItemChecklistImplementoJaExiste. Both callers test for null rather than for an empty
        /// sequence.
        /// </summary>
        async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            bool nomeFoiEncontrado = await repositorioItemChecklistImplemento.NomeExiste(atributos.Nome, cancellationToken).NoSync();

            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeItemChecklistImplementoJaExiste(atributos.Nome.Valor));

            bool checklistImplementoFoiEncontrado = await repositorioChecklistImplemento.Existe(atributos.ChecklistImplemento, cancellationToken).NoSync();

            if (!checklistImplementoFoiEncontrado)
                return Resultado.Evento(new ChecklistImplementoNaoEncontrado(atributos.ChecklistImplemento.Valor));

            return null;
        }

        /// <summary>
        /// Shared final step of both public handlers. It assumes the identity and attributes were
        /// already checked and makes no checks of its own.
        /// </summary>
        async Task<IEnumerable<EventMessage>> Handle(IdentidadeItemChecklistImplemento identidade, Atributos atributos, CancellationToken cancellationToken)
        {
            // The item is built outside the unit of work. Only Adicionar runs inside it.
            var itemChecklistImplemento = new ItemChecklistImplemento(identidade, atributos.ChecklistImplemento, atributos.Nome);

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioItemChecklistImplemento.Adicionar(itemChecklistImplemento, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event is filled from the built aggregate's own properties, so it carries the
            // wrapped values rather than the raw request fields.
            return Resultado.Evento(new ItemChecklistImplementoCadastrado(itemChecklistImplemento.Identidade.Valor, itemChecklistImplemento.IdentidadeChecklistImplemento.Valor, itemChecklistImplemento.Nome.Valor));
        }

        /// <summary>
        /// Turns the integer and string from either command into domain value objects once, so both
        /// public paths validate and persist the same values.
        /// </summary>
        readonly struct Atributos
        {
            public readonly IdentidadeChecklistImplemento ChecklistImplemento;
            public readonly NomeEntidade                  Nome;

            /// <summary>
            /// Whatever NomeEntidade or IdentidadeChecklistImplemento does with its input happens
            /// here, before any repository call.
            /// </summary>
            public Atributos(int checklistImplemento, string nome)
            {
                ChecklistImplemento = new IdentidadeChecklistImplemento(checklistImplemento);
                Nome                         = new NomeEntidade(nome);
            }
        }
    }
}
