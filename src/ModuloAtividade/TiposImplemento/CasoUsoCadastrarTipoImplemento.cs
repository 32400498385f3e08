using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloChecklist.ChecklistsImplemento.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplemento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloChecklist.AgregadoChecklistImplemento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloChecklist;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

using _ThreadingExtensions = Solribex.Domain.Model.ExtensionsToAwaitContext;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposImplemento
{
    internal sealed class CasoUsoCadastrarTipoImplemento : CommandHandler<CadastrarTipoImplemento>, CommandHandler<CadastrarTipoImplementoComIdentidade>
    {
        private readonly RepositorioTipoImplemento repositorioTipoImplemento;
        private readonly RepositorioChecklistImplemento repositorioChecklistImplemento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarTipoImplemento(RepositorioTipoImplemento repositorioTipoImplemento,
                                              RepositorioChecklistImplemento repositorioChecklistImplemento,
                                              UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoImplemento = repositorioTipoImplemento;
            this.repositorioChecklistImplemento = repositorioChecklistImplemento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }



        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoImplemento request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome, request.ChecklistImplemento);

            var erros = await _ThreadingExtensions.NoSync(PreValidacao(atributos, cancellationToken));

            if (erros != null)
                return erros;

            var identidade = await _ThreadingExtensions.NoSync(repositorioTipoImplemento.CriarNovaIdentidade(cancellationToken));

            return await _ThreadingExtensions.NoSync(Handle(identidade, atributos, cancellationToken));
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoImplementoComIdentidade request, CancellationToken cancellationToken)
        {
            var atributos = new Atributos(request.Nome, request.ChecklistImplemento);

            var erros = await _ThreadingExtensions.NoSync(PreValidacao(atributos, cancellationToken));

            if (erros != null)
                return erros;

            var identidade = new IdentidadeTipoImplemento(request.Identidade);

            var identidadeEncontrada = await _ThreadingExtensions.NoSync(repositorioTipoImplemento.Existe(identidade, cancellationToken));

            if (identidadeEncontrada)
                return Resultado.Evento(new IdentidadeTipoImplementoJaExiste(request.Identidade));

            return await _ThreadingExtensions.NoSync(Handle(identidade, atributos, cancellationToken));
        }

        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            bool nomeFoiEncontrado = await _ThreadingExtensions.NoSync(repositorioTipoImplemento.NomeExiste(atributos.Nome, cancellationToken));

            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeTipoImplementoJaExiste(atributos.Nome.Valor));

            if (atributos.ChecklistImplemento != null)
            {
                bool tipoAtividadeFoiEncontrada = await _ThreadingExtensions.NoSync(repositorioChecklistImplemento.Existe(atributos.ChecklistImplemento, cancellationToken));

                if (!tipoAtividadeFoiEncontrada)
                    return Resultado.Evento(new ChecklistImplementoNaoEncontrado(atributos.ChecklistImplemento.Valor));
            }

            return null;
        }

        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeTipoImplemento identidade, Atributos atributos, CancellationToken cancellationToken)
        {
            var tipoImplemento = new TipoImplemento(identidade, atributos.Nome, atributos.ChecklistImplemento);

            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await _ThreadingExtensions.NoSync(unitOfWork.Begin());

                await _ThreadingExtensions.NoSync(repositorioTipoImplemento.Adicionar(tipoImplemento, unitOfWork.Context));

                unitOfWork.Commit();
            }

            return Resultado.Evento(new TipoImplementoCadastrado(tipoImplemento.Identidade.Valor,
                                                                 tipoImplemento.Nome.Valor,
                                                                 tipoImplemento.ChecklistImplemento?.Valor));
        }


        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;
            public readonly IdentidadeChecklistImplemento ChecklistImplemento;


            public Atributos(string nome, int? tipoChecklistImplemento)
            {
                Nome = new NomeEntidade(nome);
                ChecklistImplemento = tipoChecklistImplemento.HasValue
                                          ? new IdentidadeChecklistImplemento(tipoChecklistImplemento.Value)
                                          : null;

            }
        }
    }
}
